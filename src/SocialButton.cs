/*
 * Button handlers that each open an external share page or a community forum page in the default
 * browser through Application.OpenURL. Start does nothing.
 */
using UnityEngine;

public class SocialButton : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

	public void ShareFB () {
		Application.OpenURL ("https://www.facebook.com/sharer/sharer.php?u=gamejolt.com/games/circle-empires/121625");
	}

	public void Tweet () {
		Application.OpenURL ("https://twitter.com/home?status=gamejolt.com/games/circle-empires/121625");
	}

	public void ShareGooglePlus () {
		Application.OpenURL ("https://plus.google.com/share?url=gamejolt.com/games/circle-empires/121625");
	}

	public void CommunityForum () {
		Application.OpenURL ("http://www.community-site.example/forum");
	}
	
}
