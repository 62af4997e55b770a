/// <summary>
/// A move; capturedType is the taken piece's code: 1 to 6 for one side, -1 to -6 for the other,
/// 0 for none.
/// </summary>
public class cgSimpleMove {
	public int capturedType;
}
