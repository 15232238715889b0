// Stand-in for the engine's standard character assets: their namespaces, one empty type each.
namespace UnityStandardAssets.Characters.FirstPerson
{
    public class FirstPersonController : UnityEngine.MonoBehaviour
    {
    }
}

namespace UnityStandardAssets.Characters.ThirdPerson
{
    public class ThirdPersonCharacter : UnityEngine.MonoBehaviour
    {
    }
}
