/// <summary>
/// Data record for one purchasable item: store id, price text, gold and diamond amounts, title and
/// description, all set by the constructor.
/// </summary>
public class Inapp
{
	public string id;
	public string price;
	public int gold;
	public string title;
	public string description;
	public int diamond;

	public Inapp(string id,string price,int gold,string title,string description,int diamond)
	{
		this.id = id;
		this.price = price;
		this.gold = gold;
		this.title = title;
		this.description = description;
		this.diamond = diamond;
	}

}
