using UnityEngine;

/// <summary>
/// Finds the cell under a world position without colliders.
/// </summary>
public interface IGridWorldConverter<TCell>
{
	TCell WorldPointToCell(Vector3 worldPos);
}
