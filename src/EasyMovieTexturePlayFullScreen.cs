/*
 * An empty component with no fields or methods, so adding it does nothing.
 */
using UnityEngine;

public class EasyMovieTexturePlayFullScreen : MonoBehaviour
{
}
