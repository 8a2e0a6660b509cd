using LitJson;

/// <summary>
/// A reply from the game server, handed to the result method by SendMessage. output is the parsed
/// reply ({"status":..,"data":{..}}), data the raw text. responseTime is the round trip in ticks
/// (100 ns); a failed request that is delivered anyway carries a negative responseTime and the
/// error text in data.
/// </summary>
public class Result
{
	public JsonData output;
	public string data;
	public long responseTime;
	public string errorMethod;
}
