using UnityEngine;
using System.Collections.Generic;

namespace Purchases {

	/// <summary>
	/// The player's vehicles with their upgrade levels, as the shop left them.
	/// </summary>
	public class PurchasesManager : MonoBehaviour {

		public static PurchasesManager Instance;

		public List<Vehicle> vehicles = new List<Vehicle> ();

		void Awake(){
			Instance = this;
		}

		public IEnumerable<Vehicle> Vehicles {
			get { return vehicles; }
		}
	}

	[System.Serializable]
	public class Vehicle {
		public int NitroLevel;
		public int ShieldLevel;
		public int ScoreMultiplierLevel;
		public bool IsUnlocked;
	}
}
