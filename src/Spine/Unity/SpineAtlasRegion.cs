/*
 * Empty PropertyAttribute marker that carries no data.
 */
using UnityEngine;

namespace Spine.Unity {
	public class SpineAtlasRegion : PropertyAttribute {
	}
}
