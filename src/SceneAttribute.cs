using UnityEngine;

/// <summary>
/// Indicate that variable should be listed into current project's build Scene List.
/// </summary>
public class SceneAttribute : PropertyAttribute
{

}
