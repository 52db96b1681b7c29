/*
 * Hands path and this transform to ModLoader.LoadMesh on its first frame, then destroys this
 * component.
 */
using System;
using UnityEngine;

public class MeshLazyLoader : MonoBehaviour
{
	private void Start()
	{
		ModLoader.LoadMesh(this.path, base.transform);
		UnityEngine.Object.Destroy(this);
	}

	public string path;
}
