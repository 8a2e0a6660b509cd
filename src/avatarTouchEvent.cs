/// <summary>
/// Called when an avatar is touched.
/// </summary>
public delegate void avatarTouchEvent(IAvatar avatar);
