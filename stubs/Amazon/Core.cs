// Stand-in for the AWS Mobile SDK for Unity's core: UnityInitializer, RegionEndpoint and Cognito credentials (no network).
using System;
using UnityEngine;

namespace Amazon {
	// Delivers the services' answers on later frames; without it no callback arrives.
	public class UnityInitializer : MonoBehaviour {
		private static UnityInitializer instance;

		public static void AttachToGameObject (GameObject gameObject) {
			instance = gameObject.AddComponent<UnityInitializer> ();
		}

		internal static void Deliver (Action answer) {
			if (instance) {
				EngineLoop.Post (answer);
			}
		}
	}

	public class RegionEndpoint {
		public static readonly RegionEndpoint USEast1 = new RegionEndpoint ();
	}
}

namespace Amazon.CognitoIdentity {
	public class CognitoAWSCredentials {
		public CognitoAWSCredentials (string identityPoolId, RegionEndpoint region) {
		}

		// No identity is cached, so there is nothing to clear.
		public void Clear () {
		}
	}
}
