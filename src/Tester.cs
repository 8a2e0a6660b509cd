/*
 * Runs a load test with a pool of Sim clients and shows live results. Start sets Connector's
 * server addresses and key. OnInitTest, OnTestStart and OnTestStop create, start and stop the
 * pool. Each frame updateSims advances mSpeed Sims in round robin. The Sims report back through
 * SetResult and SetError, which fill per-command Status entries. OnGUI writes those entries, with
 * the calls-per-second figure, to a label.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
	
public class Tester : MonoBehaviour 
{	
	private int CLIENTID;
	
	/// <summary>
	/// Per-command statistics: call count, summed and largest response time, and a count for each
	/// error status. average divides total by call, so a total of 1.5 over 3 calls gives 0.5.
	/// </summary>
	class Status
	{
		public  int 	call;
		public  float 	total;
		public 	float 	max;
		
		public 	Dictionary<long, long>	error = new Dictionary<long, long>();
		
		public float	average			{ get { return total / call; } }	
    }
	
#region [[ VAR_INSPECTOR ]]
	public float	mTestPeriod		= 2.0f;
	
	public int		mTargetCmd 		= 100;	
	
	public UIInput 	mTotal;
	public UILabel 	mCurrent;
	public UILabel 	mRunning;
	
	public UILabel	mClientID;
#endregion
	
#region [[VAR-Members]]
	/// <summary>
	/// Overwritten from the mTotal field on every OnGUI, so the count typed there is the one
	/// createSims uses.
	/// </summary>
	private int		mSimCount		= 1000;
	
	private List<Sim>	mSims 		= new List<Sim>();
	
	public 	int		mSpeed			= 5;
	
	/// <summary>
	/// total counts results in the current one-second window, and call holds the previous window's
	/// count for display.
	/// </summary>
	private int 	call;
	private int		total;
	
	private long	mStartTime		= 0;
	
	private int		mReadyCount;
	private int		mRunningCount;
	private int		mSimIndex;
	
	private Dictionary<long, Status>	mStatus = new Dictionary<long, Status>();
#endregion

#region ==== UNITY LIFE ====
	// Use this for initialization
	void Start () 
	{
		Connector.Instance.Url = "http://203.0.113.10:3000";
		Connector.Instance.Url4BossRaid = "http://203.0.113.10:3002";

		Connector.Instance.Url = "http://203.0.113.20";
		// Reads the server key from the data.etmServerKey field of the key text resource.
		string textTest = Resources.Load<TextAsset>("key").text;
		JsonData loadedData = LitJson.JsonMapper.ToObject(textTest);
		Connector.Instance.Key = (string)(loadedData["data"]["etmServerKey"]);
		
		mTotal.text = mSimCount.ToString();
		
		CLIENTID 		= 0;
	}
	
	private void OnInitTest()
	{
		initSims();
		createSims();
	}
	
	private void OnTestStart()
	{
		startSims();
		// Resetting mStartTime and clearing mStatus starts the one-second window and the
		// statistics fresh for this run.
		mStartTime = System.DateTime.Now.Ticks;
		mStatus.Clear();
	}
	
	private void OnTestStop()
	{
		stopSims();
	}
#endregion
	
#region ==== CREATE/DESTROY SIM ====
	private void createSims()
	{
		for(int i = 0; i < mSimCount; ++i)
		{
			Sim	sim = Sim.Create(i, this);
			
			mSims.Add(sim);
		}
	}
	
	private void clearSims()
	{
		for(int i = 0; i < mSims.Count; ++i)
		{
			Sim sim = mSims[i];
			
			// DestroyImmediate removes the old objects at once, before the new pool is created.
			GameObject.DestroyImmediate(sim.gameObject);
		}
		
		mSims.Clear();
	}
#endregion
	
#region ==== OPERATION SIMS ====
	private void initSims()
	{
		clearSims();
		mReadyCount = 0;
	}
	
	public void OnInitSim()
	{
		++mReadyCount;
	}
	
	public void OnStopSim()
	{
		--mRunningCount;
	}
	
	private void startSims()
	{
		mSimIndex = 0;
		mRunningCount = 0;
		
		for(int i = 0; i < mSims.Count; ++i)
		{
			Sim sim = mSims[i];
			
			// Only Sims that accept Run count as running, so a Sim still in INIT or WAIT is
			// skipped.
			if(sim.Run() == true)
			{
				++mRunningCount;				
			}
		}
	}
	
	private void stopSims()
	{
		for(int i = 0; i < mSims.Count; ++i)
		{
			Sim sim = mSims[i];
			sim.Stop();
		}
	}
	
	private void updateSims()
	{
		if(mSims.Count == 0)
		{
			return;
		}
		
		// Advances up to mSpeed Sims per frame and wraps the index. With 1000 Sims and speed 5,
		// each Sim is updated once every 200 frames.
		for(int k = 0; k < mSpeed; ++k)
		{
			if(mSimIndex >= mSims.Count)
			{
				mSimIndex = 0;
			}
			
			Sim sim = mSims[mSimIndex++];
			sim.SimUpdate();
		}
	}
#endregion
	
	// Update is called once per frame
	void Update () 
	{
		long checker = System.DateTime.Now.Ticks;
		// 10,000,000 ticks is one second, so call shows the results recorded per second.
		if(checker - mStartTime >= 10000000)
		{
			mStartTime 	= checker;
			
			call		= total;
			total		= 0;			
		}
		
		updateSims();
	}
	
	private void OnChangeTarget()
	{
		GameObject go = GameObject.Find("Target");
		if(go)
		{
			UIInput input = go.GetComponent<UIInput>();
			if(input)
			{
				mTargetCmd = int.Parse(input.text);
			}
		}
		
		// Statistics are cleared so results of the previous command do not mix with the new one.
		mStatus.Clear();
	}
	
	private void OnChangeSpeed()
	{
		GameObject go = GameObject.Find("Speed");
		if(go)
		{
			UIInput input = go.GetComponent<UIInput>();
			if(input)
			{
				mSpeed = int.Parse(input.text);
			}
		}
	}
	
	void OnGUI()
	{
		mSimCount = int.Parse(mTotal.text);
		mCurrent.text = mSimIndex.ToString();
		mRunning.text = mRunningCount.ToString();
		
		mClientID.text = CLIENTID.ToString();
		
		GameObject go = GameObject.Find("Version");
		if(go)
		{
			UILabel label = go.GetComponent<UILabel>();
			if(label)
			{
				
				// Rebuilds the whole text every frame: the per-second call count, then for each
				// command its calls, average, max and error counts by status.
				label.text = string.Empty;
				label.text += "call/sec - " + call + "\n\n";
				foreach(KeyValuePair<long, Status> kp in mStatus)
				{
					Status value = kp.Value;
					
					label.text += "=== " +kp.Key + " ===\n";
					label.text += "call - " + value.call + "\n";
					label.text += "average - " + value.average + "\n";
					label.text += "max - " + value.max + "\n";
					
					foreach(KeyValuePair<long, long> error in value.error)
					{
						label.text += "  ==> error ===\n";
						label.text += "  " + error.Key +" - " + error.Value + "\n";
					}
					
					label.text += "\n";
				}
			}
		}
	}
	
	public void SetResult(long cmd, float time)
	{
		if(mStatus.ContainsKey(cmd) == false)
		{
			mStatus[cmd] = new Status();
		}
		
		// total feeds the per-second count, while the Status entry collects the command's totals
		// and maximum.
		total++;
		mStatus[cmd].call++;
		mStatus[cmd].total += time;
		mStatus[cmd].max = Mathf.Max(mStatus[cmd].max, time);
	}
		
	public void SetError(Sim sim, long cmd, long status)
	{
		if(mStatus.ContainsKey(cmd) == false)
		{
			mStatus[cmd] = new Status();
		}
		
		if(mStatus[cmd].error.ContainsKey(status) == false)
		{
			mStatus[cmd].error[status] = 0;
		}
		
		++mStatus[cmd].error[status];
		
		// Status 700 also stops the Sim and lowers the running count here.
		if(status == 700)
		{
			sim.Stop();
			--mRunningCount;
		}
	}
}
