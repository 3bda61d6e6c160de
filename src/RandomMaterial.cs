/*
 * Assigns one material, picked at random from Materials, to this object's renderer on Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomMaterial : MonoBehaviour
{
	public List<Material> Materials;

    void Awake()
    {
		Renderer renderer = GetComponent <Renderer> ();
	    renderer.material = Materials [Random.Range(0, Materials.Count)];
    }
}
