/*
 * Mesh effect that paints every quad of a UI graphic with four random corner colours. The colours
 * are drawn anew each time ModifyMesh runs, so each rebuild gives new colours, and all quads share
 * one set.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

[AddComponentMenu("UI/Effects/GradientPlus")]
public class GradientPlus : BaseMeshEffect
{
	public GradientPlus () { }

	static void setColor(List<UIVertex> verts, int index, Color32 c)
	{
		var v = verts[index];
		v.color = c;
		verts[index] = v;
	}

	private Color32 getRndomColor()
	{
		// Random.Range with ints excludes the upper bound, so each channel runs from 0 to 254;
		// alpha is always opaque.
		int r = UnityEngine.Random.Range(0,255);
		int g = UnityEngine.Random.Range(0,255);
		int b = UnityEngine.Random.Range(0,255);
		return new Color32( (byte)r , (byte)g , (byte)b , (byte)255);
	}

	private void ModifyVertices(List<UIVertex> verts)
	{
		Color32 colorTL , colorTR , colorBR , colorBL;
		colorTL = getRndomColor();
		colorTR = getRndomColor();
		colorBR = getRndomColor();
		colorBL = getRndomColor();

		for (int i = 0; i < verts.Count; i += 6)
		{
			setColor(verts, i, colorTL);
			setColor(verts, i + 1, colorTR);
			setColor(verts, i + 2, colorBR);
			setColor(verts, i + 3, colorBR);
			setColor(verts, i + 4, colorBL);
			setColor(verts, i + 5, colorTL);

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
