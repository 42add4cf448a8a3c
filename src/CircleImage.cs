using UnityEngine.UI;

/// <summary>
/// An Image drawn clipped to a circle (the avatars); the clipping is drawing only, the sprite is
/// the Image's.
/// </summary>
public class CircleImage : Image
{
}
