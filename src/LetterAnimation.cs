/*
 * Highlights and flips a letter mesh under the mouse: Start caches the first material's colour,
 * mouse enter and exit toggle a flag that Update uses to ease the colour toward white or back, and
 * each mouse enter also starts a spin coroutine.
 */
using UnityEngine;




[System.Serializable]
public class LetterAnimation : MonoBehaviour
{
	private Color origcolor;
	private MeshRenderer myMR;
	private bool illum = false;

	public virtual void  Start()
	{
		myMR = (MeshRenderer)this.gameObject.GetComponent(typeof(MeshRenderer));
		origcolor = this.myMR.materials[0].color;
	}

	public virtual void  Update()
	{
		// Each frame closes a fraction of the gap; at 60 fps, 5/60 is about 8%.
		if (illum)
			this.myMR.materials[0].color = Color.Lerp(this.myMR.materials[0].color, Color.white, Time.deltaTime * 5);
		else
		{
			if (this.myMR.materials[0].color != this.origcolor)
				this.myMR.materials[0].color = Color.Lerp(this.myMR.materials[0].color, this.origcolor, Time.deltaTime * 5);
		}
	}

	public virtual void  OnMouseEnter()
	{
		illum = true;
		StartCoroutine(Animate());
	}

	public virtual void  OnMouseExit()
	{
		illum = false;
	}

	public virtual System.Collections.IEnumerator Animate()
	{
		//<------- Flip Letter animation
		int i = 0;
		// 180 steps of 2 degrees make one full turn; repeated mouse entries start overlapping
		// coroutines whose rotations add up.
		while (i < 180)
		{
			this.transform.Rotate(Vector3.up * 2);
			yield return new WaitForSeconds(0.01f);
            i++;
		}
	}
	
	public virtual void  Main(){}
}
