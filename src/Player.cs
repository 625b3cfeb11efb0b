using UnityEngine;

/// <summary>
/// A thing with a size on the board: food, a virus or a cell. The object's localScale shows its scale, so its
/// collider grows with it.
/// </summary>
public class Player : MonoBehaviour {
	public int foodIndex;
	int _size;

	public int size {
		get { return _size; }
		set {
			_size = value;
			transform.localScale = Vector3.one * scale;
		}
	}

	public float scale {
		get { return Parameters.inst.GetScaleBySize (size); }
	}
}
