/*
 * Holds the OK (0) and CANCEL (1) result codes beside the plugin configuration interface.
 */
namespace RenbeZo
{
    public static class BradevexPluginConstants
    {
        public const int PLUGIN_CONFIG_OK = 0;
        public const int PLUGIN_CONFIG_CANCEL = 1;
    };

    public interface IBradevexConfigurePlugin
    {
        int ConfigurePlugin();
    }
}
