/// <summary>
/// Generic contract for filling an object from a FillType value.
/// </summary>
public interface SATablePopulatable<FillType>
{
	void Populate(FillType data);
}
