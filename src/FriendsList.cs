using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The player's friends on the sign-in service: alias to display name.
/// </summary>
public class FriendsList {
	private Dictionary<string, string> names = new Dictionary<string, string>();

	public void add(string alias, string displayName){
		names[alias] = displayName;
	}

	public string[] getFriendsList(){
		return names.Keys.ToArray();
	}

	/// <summary>
	/// An unknown id is shown as it is.
	/// </summary>
	public string getDisplayName(string id){
		string displayName;
		return names.TryGetValue(id, out displayName) ? displayName : id;
	}
}
