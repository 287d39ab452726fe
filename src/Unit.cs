/// <summary>
/// One cell of the endless map: the pool type painted there, empty for none.
/// </summary>
public class Unit
{
    public string id;

    public Unit(string id)
    {
        this.id = id;
    }
}
