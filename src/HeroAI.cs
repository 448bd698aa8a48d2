using UnityEngine;

/// <summary>
/// One hero in a battle: its Hero and the health it has left.
/// </summary>
public class HeroAI {
	public Hero CurrentHero;
	public float Health;

	public HeroAI(Hero hero) {
		CurrentHero = hero;
		Health = hero.Health;
	}

	public Hero GetHeroProfile() {
		return CurrentHero;
	}

	public float GetHealthPercents() {
		return Health / CurrentHero.Health;
	}

	public bool IsAlive() {
		return Health > 0;
	}

	public void TakeDamage(float damage) {
		Health = Mathf.Max(0, Health - damage);
	}
}
