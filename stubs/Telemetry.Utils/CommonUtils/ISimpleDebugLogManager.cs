// Stand-in for the maker's debug log interface; the host hands in the implementation.
namespace Telemetry.Utils.CommonUtils.DebugLog
{
    public interface ISimpleDebugLogManager
    {
        void Write(string message);
    }
}
