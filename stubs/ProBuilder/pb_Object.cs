// Stand-in for ProBuilder's pb_Object: keeps its vertices and rebuilds a missing mesh from them.
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public partial class pb_Object : MonoBehaviour
{
	[SerializeField]
	Vector3[] _vertices;

	public void Verify()
	{
		var filter = GetComponent<MeshFilter>();
		if (filter.mesh == null)
			filter.mesh = new Mesh { vertices = _vertices };
	}
}
