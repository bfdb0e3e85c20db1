/// <summary>
/// Names three values, None, Plus and PlusPlus, valued 0 to 2 in order.
/// </summary>
public enum PlusType
{
    None,
    Plus,
    PlusPlus
}
