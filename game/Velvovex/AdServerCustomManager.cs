using System;
using UnityEngine;

namespace Velvovex
{
    /// <summary>
    /// The object of AdServer: runs its coroutines, gets its messages and drives its updates.
    /// </summary>
    public class AdServerCustomManager : MonoBehaviour
    {
        public static event Action OnLoadedActualPropertiesFromServer;

        void AdServer_OnLoadActualParameters()
        {
            if (OnLoadedActualPropertiesFromServer != null)
                OnLoadedActualPropertiesFromServer();
        }

        // A new hot-link icon may arrive after the startup timeout has raised the load above.
        void AdServerNewHotLinkLoaded()
        {
            AdServer_OnLoadActualParameters();
        }

        void Update()
        {
            AdServer.UpdatePlugin(Time.deltaTime);
            AdServer.UpdateTimeIntervalInterstitial(Time.deltaTime);

            int taps = 0;
            Touch[] touches = Input.touches;
            for (int i = 0; i < touches.Length; i++)
            {
                if (touches[i].phase == TouchPhase.Began)
                    taps++;
            }
            AdServer.UpdateTapIntervalInterstitial(taps);
        }
    }
}
