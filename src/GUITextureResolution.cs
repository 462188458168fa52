/*
 * Sets the UITexture on this object to one of two textures, chosen by the device name
 * GUIResolution.instance reports; Refresh can be rerun after Start.
 */
using UnityEngine;

public class GUITextureResolution : MonoBehaviour {
	
	//Change texture based on resolution
	
	//Public

	public Texture2D ipad;
	public Texture2D iphone;
	
	//Private
	
	private UITexture texture;
	private GUIResolution.Device device;
	private bool init;

	void Start () {

		Refresh ();
	}

	public void Refresh (){

		InitTexture ();
		device = GUIResolution.instance.GetDevice ();

		// A null device, or any name not listed, falls back to the ipad texture.
		if (device != null) {

			switch(device.name){

				case "iPad2x":
					texture.mainTexture = ipad;
				break;
				
				case "iPad":
					texture.mainTexture = ipad;
				break;
				
				case "iPhone4":
					texture.mainTexture = iphone;
				break;
				
				case "iPhone5":
					texture.mainTexture = iphone;
				break;

				case "Nexus7":
					texture.mainTexture = ipad;
				break;

				default:
					texture.mainTexture = ipad;
				break;

			}
		} else {
			texture.mainTexture = ipad;
		}
	}

	void InitTexture (){

		// Looks the component up only on the first call, so later Refresh calls reuse it.
		if (!init) {
			init = true;
			texture = transform.GetComponent<UITexture> ();
		}
	}
	
	
}
