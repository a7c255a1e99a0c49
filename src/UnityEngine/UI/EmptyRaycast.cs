/*
 * Graphic that draws nothing, yet its rect can still catch UI raycasts.
 */
using UnityEngine;

namespace UnityEngine.UI
{
    public class EmptyRaycast : Graphic
    {
        protected EmptyRaycast()
    	{
        	useLegacyMeshGeneration = false;
    	}

    	protected override void OnPopulateMesh(VertexHelper vh)
    	{
        	vh.Clear();
    	}
	}
}
