/*
 * Displays a hot-link icon from the ad server inside an NGUI texture and runs the hot link when
 * the object is clicked. Awake checks once whether UITexture has a public writable mainTexture
 * property and subscribes onLoadData to the static server-properties event. OnEnable and that
 * event both request the icon, and OnDestroy unsubscribes so the static event stops calling this
 * component.
 */
using Velvovex;
using UnityEngine;

[AddComponentMenu("AdServer/HotLink button")]
[RequireComponent (typeof (BoxCollider))]
[ExecuteInEditMode]
public class AdServerUIHotLinkButton : MonoBehaviour {
    public UITexture ApplicationIconContainer;
    private System.Reflection.PropertyInfo _v3Property;
    private bool checkedVersion = false;
    private Texture2D icon;
	
	void Awake () {
        checkNGUIVersion();
        icon = null;
        AdServerCustomManager.OnLoadedActualPropertiesFromServer += onLoadData;
	}

    void OnDestroy() {
        AdServerCustomManager.OnLoadedActualPropertiesFromServer -= onLoadData;
    }

    private void onLoadData() {
        AdServer.GetHotLinkIcon((tex) => {
            this.icon = tex;
            
            // The icon is applied only when both the container and the returned texture are
            // present.
            if (this.ApplicationIconContainer != null && this.icon != null) {
                if (_v3Property != null) { 
					// If the probe found a writable mainTexture, the texture is set through its
					// setter; otherwise it is placed on the container's material.
					_v3Property.GetSetMethod(false).Invoke(ApplicationIconContainer, new object[]{icon}); 
				} else { 
					ApplicationIconContainer.material.mainTexture = icon; 
				}
            }
        });
    }

    void OnEnable() {
        onLoadData();
    }

    void OnClick() {
        AdServer.ExecuteHotLink();
    }
	
    private void checkNGUIVersion() {
        
        // The result decides which of the two assignment paths onLoadData uses.
        System.Reflection.PropertyInfo param = typeof(UITexture).GetProperty("mainTexture",
          System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.SetProperty);
        if (param != null && param.CanWrite) {
            _v3Property = param;
        } else {
            _v3Property = null;
        }
       
        checkedVersion = true;
    }

}
