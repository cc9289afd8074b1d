/// <summary>
/// The properties a NightTween can move, named after the component and the member they drive.
/// </summary>
public enum NTPropType
{
	transformLocalScale,
	transformLocalPosition,
	transformEulerAngles,
	rectTransformAnchoredPosition,
	rectTransformSizeDelta,
	canvasGroupAlpha,
	spriteRendererColor
}
