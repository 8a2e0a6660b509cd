/*
 * Holds the data for one social-platform friend. The constructor sets the id, picture URL and
 * display name, IsInvited starts false, and all four stay settable afterwards.
 */
using UnityEngine;

public class SocialFriend {
	private string id;
	private string pictureUrl;
	private string displayName;

	private bool isInvited;

	public SocialFriend (string id, string pictureUrl, string displayName) {
		this.id = id;
		this.pictureUrl = pictureUrl;
		this.displayName = displayName;
	}

	public string Id {
		set {
			id = value;
		}
		get {
			return id;
		}
	}
	
	public string PictureUrl {
		set {
			pictureUrl = value;
		}
		get {
			return pictureUrl;
		}
	}

	public string DisplayName {
		set {
			displayName = value;
		}
		get {
			return displayName;
		}
	}

	public bool IsInvited {
		set {
			isInvited = value;
		}
		get {
			return isInvited;
		}
	}
}
