/// <summary>
/// Table populator contract: setup through Init plus a hook before cell updates.
/// </summary>
public interface SATablePopulatorInterface
{
	void Init();
	void PreUpdateCells();
}
