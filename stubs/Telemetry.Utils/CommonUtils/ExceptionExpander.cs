// Stand-in for the maker's exception formatter: the exception and each inner one as text.
using System;
using System.Text;

namespace Telemetry.Utils.CommonUtils.Log.Helpers
{
    public static class ExceptionExpander
    {
        public static string Expand(Exception exception)
        {
            var text = new StringBuilder();

            for (var current = exception; current != null; current = current.InnerException)
            {
                text.AppendLine($"{current.GetType().FullName}: {current.Message}");
                text.AppendLine(current.StackTrace);
            }

            return text.ToString();
        }
    }
}
