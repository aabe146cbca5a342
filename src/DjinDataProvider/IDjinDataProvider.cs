using System;
using System.Collections.Generic;
using Telemetry.BL.RemoteIssueCreator.ObjectModel;

namespace Telemetry.BL.RemoteIssueCreator.DjinDataProvider
{
    /// <summary>
    /// Интерфейс для получения данных Льдомета, реализованный под Хиросиму-3.
    /// </summary>
    public interface IDjinDataProvider
    {
        #region Работа с отладочными логами

        /// <summary>
        /// Получает признак возможности работать с отладочными данными Льдомета.
        /// </summary>
        bool CanGetDebugLogs { get; }

        /// <summary>
        /// Получает список файлов отладочных логов из папки логов Льдомета за определенный день.
        /// </summary>
        /// <param name="date_time"> Дата, за которую нужно получить отладочные данные. </param>
        /// <returns> Список файлов отладочных логов или null, если не удалось получить список файлов. </returns>
        Dictionary<string, string> GetDebugLogs(System.DateTime date_time);

        #endregion

        #region Работа с дампами

        /// <summary>
        /// Получает признак возможности работать с дампами Льдомета.
        /// </summary>
        bool CanGetDumps { get; }

        /// <summary>
        /// Получает список файлов-дампов из папки дампов Льдомета за определенный день.
        /// </summary>
        /// <param name="date_time"> Дата, за которую нужно получить дампы. </param>
        /// <returns> Список файлов-дампов или null, если не удалось получить список файлов-дампов. </returns>
        Dictionary<string, string> GetDumps(System.DateTime date_time);

        #endregion

        #region Работа с расписаниями

        /// <summary>
        /// Получает списки расписаний, доступных на текущей рабочей станции.
        /// </summary>
        /// <returns> Список расписаний по всем настройкам. </returns>
        List<ScheduleInfo> GetSchedules();

        /// <summary>
        /// Получает признак возможности работать с расписаниями.
        /// </summary>
        bool CanGetSchedules { get; }

        /// <summary>
        /// Получает список файлов, относящихся к расписаниям / ошибкам ДжинФабрики.
        /// </summary>
        /// <param name="date_time"> Дата, за которую требуется получить расписания ДжинФабрики. </param>
        /// <param name="shedules"> Расписания, для которых нужно получить файлы. </param>
        /// <returns> Список расписаний ДжинФабрики в формате: Название = (Имя_файла = Путь_к_файлу). </returns>
        List<Tuple<string, Dictionary<string, string>>> GetSchedules(System.DateTime date_time, IEnumerable<ScheduleInfo> shedules);

        #endregion

        #region Работа с настройками

        /// <summary>
        /// Получает список файлов, относящихся к настройкам Хиросимы/Удаленной трансляции.
        /// </summary>
        /// <returns> Список файлов настроек. </returns>
        Dictionary<string, string> GetSettings();

        #endregion

        #region Работа с инофрмацией о программе

        /// <summary>
        /// Получает информацию о приложении.
        /// </summary>
        /// <returns> Информация о приложении. </returns>
        AppInfo GetAppInfo();

        #endregion

        #region Работа с информацией о пользователе

        /// <summary>
        /// Сохраняет информацию о пользователе, отправившем письмо об ошибке.
        /// </summary>
        /// <param name="login"> Логин пользователя. </param>
        /// <param name="password"> Пароль пользователя. </param>
        void SaveUserInfo(string login, string password);

        /// <summary>
        /// Получает информацию о пользователе, отправившем последнее письмо об ошибке.
        /// </summary>
        /// <returns> Информация о пользователе. </returns>
        Tuple<string, string> GetUserInfo();

        #endregion
    }
}
