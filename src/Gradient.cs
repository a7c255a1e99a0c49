/*
 * Mesh effect that recolours each quad of a UI graphic with topColor and bottomColor, and can fade
 * both alphas to zero in a coroutine. The fade calls SetVerticesDirty so that ModifyMesh reapplies
 * the colours.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[AddComponentMenu("UI/Effects/Gradient")]
public class Gradient : BaseMeshEffect
{
	[SerializeField]
	private Color32 topColor = Color.white;
	[SerializeField]
	private Color32	bottomColor = Color.black;

    public Gradient() { }

	public void SetDoFade(float timer)
	{
		// The fade is skipped unless both alphas are 255, so a partly faded gradient cannot be
		// faded again.
		if(topColor.a == 255 && bottomColor.a == 255)
		{
			StartCoroutine(FadeIE(timer));
		}
	}

	IEnumerator FadeIE(float timer)
	{
		float timeT = 0;

		float topOriginA = topColor.a;
		float bottomOriginA = bottomColor.a;

		while(timeT < timer)
		{
			// Fifty steps: with timer 1, both alphas drop by about 5 every 0.02 seconds.
			yield return new WaitForSeconds(timer/50);
			timeT += timer/50;
			topColor.a = (byte)Mathf.Lerp(topOriginA, 0, timeT / timer);
			bottomColor.a = (byte)Mathf.Lerp(bottomOriginA, 0, timeT / timer);
			graphic.SetVerticesDirty();
		}

		// If any top alpha remains after the loop, both colours are set fully transparent.
		if(topColor.a > 0)
		{
			topColor = new Color(topColor.r , topColor.g , topColor.b , 0);
			bottomColor = new Color(topColor.r , topColor.g , topColor.b , 0);
		}
		
	}

	static void setColor(List<UIVertex> verts, int index, Color32 c)
	{
		var v = verts[index];
		v.color = c;
		verts[index] = v;
	}


	private void ModifyVertices(List<UIVertex> verts)
	{
		// Assumes the stream holds six vertices per quad, as two triangles, so its count must be a
		// multiple of six.
		for (int i = 0; i < verts.Count; i += 6)
		{
			setColor(verts, i, topColor);
			setColor(verts, i + 1, topColor);
			setColor(verts, i + 2, bottomColor);
			setColor(verts, i + 3, bottomColor);
			setColor(verts, i + 4, bottomColor);
			setColor(verts, i + 5, topColor);

		}
	}


	public override void ModifyMesh(VertexHelper vh)
	{
		if (!IsActive())
		{
			return;
		}

		List<UIVertex> verts = new List<UIVertex>(vh.currentVertCount);
		vh.GetUIVertexStream(verts);

		ModifyVertices(verts);

		vh.Clear();
		vh.AddUIVertexTriangleStream(verts);
	}
}
