/*
 * Ini moves the linked DThorn onto this object's position and hands it the move type and delay.
 * Nothing runs per frame.
 */
using UnityEngine;

public class ItemMap_DThornRay : MonoBehaviour {

    public ItemMapDThorn1 DThorn;
    Vector2 ThornSize;

    Vector2 ColSize;
    BoxCollider2D myCol;

    void Start()
    {

    }

    public void Ini(string moveType,float delay)
    {
        myCol = GetComponent<BoxCollider2D>();
        DThorn.transform.position = transform.position;
        DThorn.Ini(moveType,delay);
    }

    void Update()
    {
    }
}
