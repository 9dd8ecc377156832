/// <summary>
/// A gesture component of an object; disabled, its gesture does not reach the object.
/// </summary>
public class InputController : InputSpecialization
{
}
