using System.Linq;

namespace RenbeZo
{
    /// <summary>
    /// The only return path from plugins to the host. Messages flow one way and do not block, and
    /// false means the notification failed.
    /// </summary>
    public interface IBradevexPluginCallback
    {
        // This function is called by the third party DLL, and is the object over which
        // messages from the plugin are sent back to the client program.  Currently all
        // messaging is one sided (ie one direction) and asynchronous (commands are sent
        // off without blocking the sender and without waiting for a response).
        //
        // input: Information for the update sent by the third party plugin
        // output: True if the notification succeeded, otherwise false
        bool NotifyClient(BradevexImageMatchInfo imageMatch);
    }
}
