/*
 * Sends bookShelfItemClicked with this item's productIndex to the bookshelf object when clicked.
 */
using UnityEngine;

[System.Serializable()]
public class BookShelfItem : MonoBehaviour
{
	public GameObject mainPicture;
	public GameObject tick;
	public GameObject strap;
	public int productIndex;
	public GameObject bookShelf;
	public virtual void onClick( )
	{
		bookShelf.SendMessage( "bookShelfItemClicked", productIndex );
	}
}
