/// <summary>
/// Generic visitor contract whose Visit method receives items of type T.
/// </summary>
public interface IGetBundlesVisitor<T>
{
	void Visit(T item);
}
