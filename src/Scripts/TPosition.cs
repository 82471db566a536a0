/// <summary>
/// A grid coordinate with an optional height. Up and Down change y by one, while Left, Right and
/// GetOffset change x and y, and each returns a new position without height. GetHeight gives 0 when
/// no height is set, and ToString adds the height only when present, e.g. TPosition(3, 4) or
/// TPosition(3, 4, 2).
/// </summary>
public class TPosition
{
	private int x;
	private int y;
	private int? height = null;
	public TPosition(int x, int y)
	{
		this.x = x;
		this.y = y;
	}
	public TPosition(int x, int y, int height)
	{
		this.x = x;
		this.y = y;
		this.height = height;
	}
	public int GetX()
	{
		return this.x;
	}
	public int GetY()
	{
		return this.y;
	}
	public int GetHeight()
	{
		return this.height!=null ? (int)this.height : 0;
	}
	public bool HasHeight()
	{
		return this.height!=null;
	}
	public TPosition GetUp()
	{
		return new TPosition(GetX(),GetY()+1);
	}
	public TPosition GetDown()
	{
		return new TPosition(GetX(),GetY()-1);
	}
	public TPosition GetLeft()
	{
		return new TPosition(GetX()-1,GetY());
	}
	public TPosition GetRight()
	{
		return new TPosition(GetX()+1,GetY());
	}
	public TPosition GetOffset(int x, int y) {
		return new TPosition(GetX()+x,GetY()+y);
	}
	public override string ToString()
	{
		return "TPosition("+this.x+", "+this.y+((this.HasHeight()) ? ", "+this.height : string.Empty)+")";
	}
}
