using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The world map: a marker per city showing its status, and the marker clicks that open the city,
/// buildings, event and trade windows.
/// </summary>
public class MapController : MonoBehaviour {
	public static MapController Instance;

	/// <summary>
	/// Marker i shows the i-th city by ID.
	/// </summary>
	public List<Text> CityMarkers = new List<Text>();

	void Awake() {
		Instance = this;
	}

	void Start() {
		ServerController.OnMapUpdated += UpdateCities;
	}

	void OnDestroy() {
		ServerController.OnMapUpdated -= UpdateCities;
	}

	public void UpdateCities() {
		List<City> cities = new List<City>(WorldController.Instance.Cities);
		cities.Sort((a, b) => a.ID.CompareTo(b.ID));
		for (int i = 0; i < cities.Count && i < CityMarkers.Count; i++) {
			CityMarkers[i].text = TextController.Instance.getText(cities[i].Name) + ": "
				+ TextController.Instance.getText("Map_Status_" + cities[i].Status);
		}
	}

	/// <summary>
	/// A captured city opens its buildings; an available or riot city opens the city window.
	/// </summary>
	public void SelectCity(int id) {
		City city = WorldController.Instance.GetCity(id);
		WorldController.Instance.SetCurrentCity(city);
		if (city.Status == BuildingStatus.Captured) {
			Interface.Instance.OpenBuildingsWindow();
		} else {
			Interface.Instance.OpenCityWindow();
		}
	}

	public void SelectEvent(int id) {
		GameEvent gameEvent = WorldController.Instance.Events.Find(e => e.DynamicID == id);
		MainController.CurrentEvent = gameEvent;
		OnlineBuffer.Instance.EventNPCList = gameEvent.NPCList;
		if (gameEvent.GetEventType() == TypeOfEvent.Battle) {
			Interface.Instance.OpenBattleEventWindow();
		} else {
			Interface.Instance.OpenTradeWindow();
		}
	}
}
