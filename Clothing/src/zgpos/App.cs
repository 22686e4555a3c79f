using System.Reflection;
using solroLor;
using solroLor.Controls;
using solroLor.Model;
using zgpos.ProgramTemplate;

namespace zgpos
{
    public static class App
    {
        /// <summary>
        /// Records the running program in CommonApp and starts MqttCore when the local config's
        /// isMqtt is 1.
        /// </summary>
        public static void Init(ProgramTemplateClass program, Assembly assembly, bool isProduct, string setupPackage)
        {
            CommonApp.MainClass = program;
            CommonApp.Assembly = assembly;
            CommonApp.ISPRODCT = isProduct;
            CommonApp.SetupPackge = setupPackage;
            CommonApp.systemTitle = program.Name;
            if (ConfigManager.Instance.Mqtt == 1)
                CommonApp.Mqtt = new MqttCore();
        }
    }
}
