/// <summary>
/// The product of a purchase kept between the request and its result, for the analytics log.
/// </summary>
public class ProductData
{
	public string tag;
	public string mrsl;
	public string pCode;
}
