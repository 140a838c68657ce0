/// <summary>
/// A negative value passes when the product state named by event_name is missing. Zero or positive
/// passes when it is present.
/// </summary>
public class purchased_product : Parameter
{
	public purchased_product(string stat, string event_name, float value) : base(stat, event_name, value)
	{
	}

	public override bool Verify()
	{
		return (value < 0f) ? (!SaveLoadXML.HasStateProduct(this.event_name)) : SaveLoadXML.HasStateProduct(this.event_name);
	}
}
