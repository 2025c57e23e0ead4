// Stand-in for Spine's Unity runtime (Spine.Unity), not its code: a renderer, so only what the game names, plain.
using UnityEngine.UI;

namespace Spine.Unity
{
    public class SkeletonGraphic : MaskableGraphic
    {
    }
}
