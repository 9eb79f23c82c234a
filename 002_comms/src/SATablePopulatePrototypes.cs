/// <summary>
/// /Returns the cell that the table will add as part of it's list
/// Note that the loop must call "GetPooledNonUIGameObject" ONLY AFTER it has created the
/// object to be returned, due to Unity's parent / child recursive scaling bugs with the grid / table
/// </summary>
/// <param name="table">Table.</param>
/// <param name="item">Item.</param>
/// <param name="cellIndex"></param>
public delegate UnityEngine.GameObject SATablePopulateCellHandle<T>(SAPooledUITable 
	table, T item, int cellIndex);
	
	/// <summary>
/// Returns the cell that the table will add as part if it's list
/// Note that the loop must call "GetPooledNonUIGameObject" ONLY AFTER it has created the 
/// object to be returned, due to Unity's parent / child recursive scaling bugs with the grid / table
/// </summary>
/// <param name="table">Table.</param>
/// <param name="sectionIndex">section index</param>
public delegate UnityEngine.GameObject SATablePopulateSectionHandle(
SAPooledUITable table, int sectionIndex);

/// <summary>
/// /Returns the section row that the table will add as part of it's list
/// Note that the loop must call "GetPooledNonUIGameObject" ONLY AFTER it has created the
/// object to be returned, due to Unity's parent / child recursive scaling bugs with the grid / table
/// </summary>
/// <param name="table">Table.</param>
/// <param name="item">Item.</param>
/// <param name="sectionIndex">Section index.</param>
/// <param name="rowIndex">Row index.</param>
public delegate UnityEngine.GameObject SATablePopulateSectionRowHandle<T>(
SAPooledUITable table, T item, int sectionIndex, int rowIndex);
