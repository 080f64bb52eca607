/*
 * Holds build and server settings in a ScriptableObject asset loaded from Resources. The static s_
 * fields are the defaults: they initialise the instance fields, and Reset copies them back.
 * Instance loads the asset named Go.Setting on first use and caches it.
 */
using System;
using UnityEngine;

namespace Gokit
{
    [Serializable]
    public class Setting : ScriptableObject
    {
        public enum BuildTarget {
            Android, iOS, Windows, Mac, Web
        }

        #region static value
        /// <summary>
        /// Stays null when the asset is missing, so each later access to Instance tries the load
        /// again and logs again.
        /// </summary>
        private static Setting s_Instance = null;

        private static string s_BuildVersion = string.Empty;
        private static float s_Error_Retry_Time = 2.0f;
        private static BuildTarget s_Platform = BuildTarget.Android;
        private static string s_Output_Path = "/../Build";
        private static bool s_Define_GoDebug = false;
        private static bool s_Define_GoResources = false;
        private static bool s_Use_Game_Server = false;
        private static string s_ServerIP_Live = "8.8.8.8";
        private static string s_ServerIP_Test = "192.0.0.0";
        #endregion

        public string BuildVersion = s_BuildVersion;
        public float Error_Retry_Time = s_Error_Retry_Time;
        public BuildTarget Platform = s_Platform;
        public string Output_Path = s_Output_Path;
        public bool Define_GoDebug = s_Define_GoDebug;
        public bool Define_GoResources = s_Define_GoResources;
        public bool Use_Game_Server = s_Use_Game_Server;
        public string ServerIP_Live = s_ServerIP_Live;
        public string ServerIP_Test = s_ServerIP_Test;

        public static Setting Instance {
            get {
                if (s_Instance == null) {
                    // The assignment stores the loaded asset, and the Unity object test treats a
                    // missing one as false.
                    if (!(s_Instance = Resources.Load<Setting>("Go.Setting"))) {
                        Debug.LogError("Not Define Resources/Go.Setting.asset");
                        return null;
                    }
                }
                return s_Instance;
            }
        }

        public string GetOutputPath()
        {
            // Example: dataPath /Proj/Assets with the default Output_Path and Platform Android
            // gives /Proj/Assets/../Build/Android.
            return Application.dataPath + Output_Path + "/" + Platform.ToString();
        }

        /// <summary>
        /// Puts every serialized field back to its static default and logs the resulting output
        /// path.
        /// </summary>
        public void Reset() {
            BuildVersion = s_BuildVersion;
            Error_Retry_Time = s_Error_Retry_Time;
            Platform = s_Platform;
            Output_Path = s_Output_Path;
            Define_GoDebug = s_Define_GoDebug;
            Define_GoResources = s_Define_GoResources;
            Use_Game_Server = s_Use_Game_Server;
            ServerIP_Live = s_ServerIP_Live;
            ServerIP_Test = s_ServerIP_Test;

            Debug.Log("Setting.Reset():" + GetOutputPath());
        }

        protected void OnEnable() {

        }

    } // Setting
} // Gokit
