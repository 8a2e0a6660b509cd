using LitJson;

public class NetUtil
{
	/// <summary>
	/// Opens the request object and writes the fields every request carries (cmd, kakao_id,
	/// user_no, session). The caller adds its own fields and closes it with WriteObjectEnd.
	/// </summary>
	public static JsonWriter GetDefaultJsonWriter( int cmd )
	{
		UserInfo user = GameInfo.Instance.mUserInfo;

		JsonWriter writer = new JsonWriter();
		writer.WriteObjectStart();
		writer.WritePropertyName("cmd");		writer.Write( cmd );
		writer.WritePropertyName("kakao_id");	writer.Write( user.mKakaoId );
		writer.WritePropertyName("user_no");	writer.Write( user.mUserNo );
		writer.WritePropertyName("session");	writer.Write( user.mSession );
		return writer;
	}

	public static JsonWriter GetDefaultJsonWriter( CMD cmd )
	{
		return GetDefaultJsonWriter( (int)cmd );
	}

	public static JsonWriter GetDefaultJsonWriter( COMMAND cmd )
	{
		return GetDefaultJsonWriter( (int)cmd );
	}
}
