/// <summary>
/// Holds product, sign-in, user and request-id strings for purchase calls.
/// </summary>
public class HWMessage {
	public readonly string ProductName = "火车总动员完整版";
	public string SignIn = string.Empty;
	public string UserName = string.Empty;
	public string RequestId = string.Empty;
}
