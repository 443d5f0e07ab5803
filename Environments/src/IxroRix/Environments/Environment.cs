/*
 * Supplies the endpoints, the login provider profile and the environment name for the running
 * build, chosen by the environmentType of one singleton instance. The first instance to wake
 * becomes Singleton and records the environment in crash report metadata. Static properties read
 * Singleton on every call, so their results follow its current environmentType. Environment must
 * wake before these properties are read. Other components read the environment name to label the
 * build.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
using Object = System.Object;
using Unity.Collections;
using UnityEngine.CrashReportHandler;

namespace IxroRix.Environments
{
    public class Environment : MonoBehaviour
    {
        private static string environmentFile = Application.streamingAssetsPath + "/Environment/Environment.json";

        [ReadOnly]
        private EnvironmentType environmentType = EnvironmentType.Production;

        /// <summary>
        /// Assigned only by the first Awake. The URL and provider properties dereference it
        /// directly, so reading them before that throws NullReferenceException, while
        /// EnvironmentName returns null instead.
        /// </summary>
        public static Environment Singleton;

        /// <summary>
        /// Numbering starts at 1, so default(EnvironmentType), which is 0, matches no member and
        /// falls to the default branch of each switch below.
        /// </summary>
        public enum EnvironmentType
        {
            Development = 1,
            Staging,
            Production
        }

        public static string VoxieApiUrlDev = "https://api-dev.game.example";
        public static string VoxieApiUrlStaging = "https://api-staging.game.example";
        public static string VoxieApiUrlProduction = "https://api.game.example";

        public static string LoginProvider
        {
            get
            {
                // Do not change below "oidc-cognito" as it identifies the provider profile, is not a URL
                switch (Singleton.environmentType)
                {
                    case EnvironmentType.Development:
                        return "oidc-cognito";
                    // Only Development has its own case, so Staging and Production both get the
                    // production profile.
                    default:
                        return "oidc-cognito-prod";
                }
            }
        }

        /// <summary>
        /// Returns the member name, e.g. "Production", which callers compare against
        /// EnvironmentType.Production.ToString().
        /// </summary>
        public static string EnvironmentName => Singleton?.environmentType.ToString();
        
        public static string ClientBucketUrl
        {
            get
            {
                switch (Singleton.environmentType)
                {
                    case EnvironmentType.Development:
                        return "https://dev-uploads.game.example/";
                    case EnvironmentType.Staging:
                        return "https://staging-uploads.game.example/";
                    case EnvironmentType.Production:
                    default:
                        return "https://prod-uploads.game.example/";
                }
            }
        }

        public static string VoxieApiUrl
        {
            get
            {
                switch (Singleton.environmentType)
                {
                    case EnvironmentType.Development:
                        return VoxieApiUrlDev;
                    case EnvironmentType.Staging:
                        return VoxieApiUrlStaging;
                    // Production shares its branch with default, so any value outside the enum
                    // resolves to the production endpoint.
                    case EnvironmentType.Production:
                    default:
                        return VoxieApiUrlProduction;
                }
            }
        }

        public static string LoginUrl
        {
            get
            {
                switch (Singleton.environmentType)
                {
                    case EnvironmentType.Development:
                        return "https://dev-login.game.example/";
                    case EnvironmentType.Staging:
                        return "https://staging-login.game.example/";
                    case EnvironmentType.Production:
                    default:
                        return "https://login.game.example/";
                }
            }
        }

        //Get the Unity Environment
        public static string UnityEnvironment
        {
            get
            {
                switch (Singleton.environmentType)
                {
                    case EnvironmentType.Development:
                        return "development";
                    case EnvironmentType.Staging:
                        return "staging";
                    case EnvironmentType.Production:
                    default:
                        return "production";
                }
            }
        }


        /// <summary>
        /// A later instance destroys its whole GameObject and returns before touching Singleton, so
        /// the first instance keeps control.
        /// </summary>
        void Awake()
        {
            if (Singleton != null)
            {
                Destroy(gameObject);
                return;
            }

            Singleton = this;

            // Every Awake that reaches this line sets Production, so after it the properties above
            // take their Production or default branches.
            environmentType = EnvironmentType.Production;

            //Set User Metadata
            CrashReportHandler.SetUserMetadata("Environment", environmentType.ToString());

            // There is no default case, so a value outside the enum logs nothing.
            switch (environmentType)
            {
                case EnvironmentType.Development:
                    Debug.Log("Development Environment");
                    break;
                case EnvironmentType.Staging:
                    Debug.Log("Staging Environment");
                    break;
                case EnvironmentType.Production:
                    Debug.Log("Production Environment");
                    break;
            }
        }
    }
}
