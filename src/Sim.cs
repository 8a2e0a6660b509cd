/*
 * Simulates one client against a server for load testing, stepped by Tester through SimUpdate. The
 * state is held as an int. INIT sends an init request, WAIT idles while a reply is pending, READY
 * waits for Run, and RUNNING sends the request for Tester's target command. Each request names a
 * result method that receives the reply. That method reports timings or errors to Tester and sets
 * the next state. A 404 on init leads to registration and hero creation before READY.
 */
using UnityEngine;
using LitJson;

public class Sim : MonoBehaviour 
{
	/// <summary>
	/// mState holds these values cast to int: STOP is -1, and WAIT through RUNNING are 0 to 3.
	/// </summary>
	private enum SimState
	{
		STOP = -1,
		WAIT,
		INIT,
		READY,
		RUNNING,
	}
	
	public	Tester	mTester;
	
	public	int		mState;		// current state
	private UserInfo mUser;
	public static Sim Create(int idx, Tester tester)
	{
		GameObject obj = new GameObject();
		Sim sim = obj.AddComponent<Sim>();
		
		sim.mTester = tester;
		sim.mUser = new UserInfo();
		// The id is the first seven characters of the device identifier followed by the index, so
		// index 12 ends in 12 and each Sim on one device gets a distinct id.
		sim.mUser.mKakaoId = SystemInfo.deviceUniqueIdentifier.Substring(0, 7) + idx;
		
		return sim;
	}
	
	// Use this for initialization
	void Start () 
	{
		mUser.mSession = string.Empty;
		// Moving to INIT makes the first SimUpdate after Start send the init request.
		mState = (int)SimState.INIT;
	}
	
#region RUN
	public bool Run()
	{
		// Only a READY or STOP Sim can start. Any other state returns false, so Tester counts only
		// the Sims that started.
		if(mState != (int)SimState.READY && mState != (int)SimState.STOP)
		{
			return false;
		}
		
		mState = (int)SimState.RUNNING;
		
		return true;
	}
	
	public void Stop()
	{
		mState = (int)SimState.STOP;
	}
	
	private void ReturnRunning()
	{
		// A STOP set while a request was pending stays in place, so Stop wins over a late reply.
		if(mState != (int)SimState.STOP)
		{
			mState = (int)SimState.RUNNING;
		}
	}
#endregion
	
	/// <summary>
	/// Does nothing in STOP, WAIT and READY. RUNNING sends one request per call, after which the
	/// Sim sits in WAIT until its reply arrives.
	/// </summary>
	public void SimUpdate () 
	{
		switch(mState) 
		{
		case (int)SimState.STOP:
			break;
			
		case (int)SimState.WAIT:
			break;
			
		case (int)SimState.INIT:
			tryInit();
			break;
			
		case (int)SimState.READY:
			break;
			
		case (int)SimState.RUNNING:
			callTest();
			break;
		}
}
	
#region request
	void connectorError(string error) {
		Debug.Log(error);
		Stop();
	}
	
	void tryInit()
	{
		// request init
		JsonWriter js = new JsonWriter();
		js.WriteObjectStart();
		
			js.WritePropertyName("cmd");
			js.Write(1100); // init
			js.WritePropertyName("status");
			js.Write(200);
			js.WritePropertyName("data");
			
			js.WriteObjectStart();
				js.WritePropertyName("usernumber");
				js.Write("1003");
				js.WritePropertyName("session");
				js.Write("YOUR_SESSION_TOKEN");
		
			js.WriteObjectEnd();
		js.WriteObjectEnd();
		
		Connector.Instance.Query(js.ToString(), this.gameObject, "resultInit");
		// Switching to WAIT keeps SimUpdate from resending until the reply changes the state.
		mState = (int)SimState.WAIT;
	}
	
	void callTest()
	{
		// Only target commands 100 and 300 send a request. Any other value leaves the Sim RUNNING
		// without sending anything.
		switch(mTester.mTargetCmd) 
		{
		case 100:
			tryGetVersion();
			break;
			
		case 300:
			tryLogin();
			break;
		}
	}
	
	void resultInit(Result res)
	{
		int cmd = 300;		
		
		// A 404 status goes to registration instead of failing. Any other non-200 status is
		// reported, and this Sim stops.
		int status = (int)res.output["status"];
		if(status != 200) 
		{
			if(status == 404)
			{
				tryRegister();
				return;
			}
			else
			{
				mTester.SetError(this, cmd, status);
				mTester.OnStopSim();
				mState = (int)SimState.STOP;
				return;
			}
		}
		
		// responseTime is divided by 10,000,000, so 2,500,000 becomes 0.25 before Tester adds it
		// to that command's totals.
		mTester.SetResult(cmd, res.responseTime / 10000000.0f);
		mState = (int)SimState.READY;
	}
	
	void tryGetVersion()
	{
		JsonWriter js = new JsonWriter();
		js.WriteObjectStart();
		
			js.WritePropertyName("cmd");
			js.Write(100);
				
		js.WriteObjectEnd();
		
		Connector.Instance.Query(js.ToString(), this.gameObject, "resultVersion");
		mState = (int)SimState.WAIT;
	}
	
	void resultVersion(Result res)
	{
		int cmd = 100;
		
		int status = (int)res.output["status"];
		if(status != 200) 
		{
			mTester.SetError(this, cmd, status);
		}
		else
		{
			mTester.SetResult(cmd, res.responseTime / 10000000.0f);
		}
		
		// Returning to RUNNING makes the next SimUpdate send the same command again.
		ReturnRunning();
	}
	
	void tryLogin()
	{
		JsonWriter js = new JsonWriter();
		js.WriteObjectStart();
		
			js.WritePropertyName("cmd");
			js.Write(300);
			
			js.WritePropertyName("kakao_id");
			js.Write(mUser.mKakaoId);
			
		js.WriteObjectEnd();
		
		Connector.Instance.Query(js.ToString(), this.gameObject, "resultLogin");
		mState = (int)SimState.WAIT;
	}
	
	void resultLogin(Result res)
	{
		int cmd = 300;		
		
		int status = (int)res.output["status"];
		if(status != 200) 
		{
			mTester.SetError(this, cmd, status);
			mTester.OnStopSim();
			mState = (int)SimState.STOP;
			return;
		}
		
		// Stores the user number and session from the reply's data object for later requests.
		mUser.mUserNo = (int)res.output["data"]["user_no"];
		mUser.mSession = (string)res.output["data"]["session"];
		
		mTester.SetResult(cmd, res.responseTime / 10000000.0f);
		ReturnRunning();
	}
	
	void tryRegister()
	{
		// The nick is the seven-character device prefix followed by the id, and the id already
		// begins with that prefix.
		string nick = SystemInfo.deviceUniqueIdentifier.Substring(0, 7) + mUser.mKakaoId;
		
		JsonWriter js = new JsonWriter();
		js.WriteObjectStart();
		
			js.WritePropertyName("cmd");
			js.Write(310);
			
			js.WritePropertyName("kakao_id");
			js.Write(mUser.mKakaoId);
			
			js.WritePropertyName("nick");
			js.Write(nick);
				
		js.WriteObjectEnd();
		
		// The state is still WAIT from the init request, so nothing is resent while registration
		// and hero creation are in flight.
		Connector.Instance.Query(js.ToString(), this.gameObject, "resultRegister");
	}
	
	void resultRegister(Result res)
	{
		int cmd = 310;
		
		int status = (int)res.output["status"];
		if(status != 200) 
		{
			mTester.SetError(this, cmd, status);
			mTester.OnStopSim();
			mState = (int)SimState.STOP;
			return;
		}
		
		mUser.mUserNo = (int)res.output["data"]["user_no"];
		
		mTester.SetResult(cmd, res.responseTime / 10000000.0f);

		createHero();
	}
	
	void createHero()
	{
		JsonWriter js = new JsonWriter();
		js.WriteObjectStart();
		
			js.WritePropertyName("cmd");
			js.Write(515);
			
			js.WritePropertyName("kakao_id");
			js.Write(mUser.mKakaoId);
			
			js.WritePropertyName("user_no");
			js.Write(mUser.mUserNo);
			
			js.WritePropertyName("hero_info_no");
			// Random.value lies in [0, 1], so this picks 1000 to 1004, or 1005 when the value is
			// exactly 1.
			js.Write(1000 + Mathf.FloorToInt(Random.value * 5.0f));
				
		js.WriteObjectEnd();
		
		Connector.Instance.Query(js.ToString(), this.gameObject, "resultCreateHero");
	}
	
	void resultCreateHero(Result res)
	{
		int cmd = 515;
		
		int status = (int)res.output["status"];
		if(status != 200) 
		{
			mTester.SetError(this, cmd, status);
			mTester.OnStopSim();
			mState = (int)SimState.STOP;
			return;
		}
		
		// Keeps the session from this reply and becomes READY, ending the registration path the
		// same way a successful init does.
		mUser.mSession = (string)res.output["data"]["session"];
		mTester.SetResult(cmd, res.responseTime / 10000000.0f);
		mState = (int)SimState.READY;
	}
#endregion	
	
}
