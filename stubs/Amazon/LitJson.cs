// Stand-in for the AWS Mobile SDK for Unity's bundled LitJson, handing on to the LitJson package.
namespace ThirdParty.Json.LitJson {
	public static class JsonMapper {
		public static string ToJson (object obj) {
			return global::LitJson.JsonMapper.ToJson (obj);
		}

		public static T ToObject<T> (string json) {
			return global::LitJson.JsonMapper.ToObject<T> (json);
		}
	}
}
