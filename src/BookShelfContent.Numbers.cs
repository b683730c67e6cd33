/// <summary>
/// The rest of BookShelfContent: the digit test used when reading an App Store id from a link.
/// </summary>
public partial class BookShelfContent
{
	public virtual bool isNumber( char c )
	{
		return c >= '0' && c <= '9';
	}
}
