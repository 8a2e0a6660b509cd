using UnityEngine;

/// <summary>
/// Skill counter badge on an actor info box; ActorInfoBox hides it until used.
/// </summary>
public class SkillCounter : MonoBehaviour
{
}
