/*
 * Graphic that clears its mesh and skips dirty marking, so it renders nothing while remaining a
 * Graphic for UI raycasts.
 */
using UnityEngine.UI;

namespace Valratra.UI
{
	public class NonDrawingGraphic : Graphic
	{
		public override void SetMaterialDirty () { return; }
		public override void SetVerticesDirty () { return; }

		protected override void OnPopulateMesh (VertexHelper vh)
		{
			vh.Clear ();
		}
	}
}
