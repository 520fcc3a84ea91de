using UnityEngine;

public class ZFighter : MonoBehaviour {

	public bool isFixed = false;
	Material[] materials;

	/// <summary>
	/// Each call shifts material i by i, alternately adding and subtracting. For i = 3, 2000
	/// becomes 2003, then 2000.
	/// </summary>
	public void FixRenderQueue()
	{
		// The shifts are taken back from the same materials they were added to.
		if (!isFixed || materials == null)
			materials = FindObjectsOfType<Material> ();
		for (int i = 0; i < materials.Length; i++) {
			if(isFixed == true){
				materials[i].renderQueue = materials[i].renderQueue + (-i);
			} else if(isFixed == false){
				materials[i].renderQueue = materials[i].renderQueue + (i);
			}
			
		}

		isFixed = !isFixed;
	}
}
