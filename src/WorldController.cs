using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The world map's cities and events as the server sent them, and the city the windows show.
/// </summary>
public class WorldController : MonoBehaviour {
	public static WorldController Instance;

	public List<City> Cities = new List<City>();
	public List<GameEvent> Events = new List<GameEvent>();
	public City CurrentCity;

	void Awake() {
		Instance = this;
	}

	public City GetCity(int id) {
		return Cities.Find(c => c.ID == id);
	}

	public void SetCurrentCity(City city) {
		CurrentCity = city;
	}

	public int GetFirstCityID() {
		int first = int.MaxValue;
		foreach (City city in Cities) first = Mathf.Min(first, city.ID);
		return Cities.Count > 0 ? first : 0;
	}

	/// <summary>
	/// The last island is the city with the highest ID.
	/// </summary>
	public int GetLastIslandID() {
		int last = 0;
		foreach (City city in Cities) last = Mathf.Max(last, city.ID);
		return last;
	}
}
