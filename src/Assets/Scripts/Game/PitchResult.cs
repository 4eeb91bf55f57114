/// <summary>
/// Three outcomes a single pitch can have: ball, strike or contact.
/// </summary>
public enum PitchResult
{
    Ball,
    Strike,
    Contact
}
