/*
 * The logger that the library's caller hands to Logging.Initialize. Logging passes it the messages
 * of the types it does not show itself.
 */
namespace BraroTec.ProcessingService.Common.Logging
{
    public interface ILogger
    {
        void Error(string message);

        void Warning(string message);

        void Info(string message);
    }
}
