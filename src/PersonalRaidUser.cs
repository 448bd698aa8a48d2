/*
 * Wraps a raid participant with a hero array sized in advance. setHeroesCount must run before
 * addUnit, and both setters return the instance so calls can be chained.
 */
using System;
using System.Collections.Generic;

public class PersonalRaidUser {
	private RushUser user;
	private Hero[] userHeroes;
	private int curUnitIndex;

	public PersonalRaidUser() {

	}

	public PersonalRaidUser setUser( RushUser user ) {
		this.user = user;
		return this;
	}

	public PersonalRaidUser setHeroesCount( int count ) {
		userHeroes = new Hero[count];
		return this;
	}

	public Hero[] GetAllUnits() {
		return userHeroes;
	}
	public void SetAllUnits(List<Hero> Units)
	{
		userHeroes = Units.ToArray();
	}
	public RushUser User {
		get { return user; }
	}

	public void addUnit( Hero hero ) {
		// Writes at the cursor and then advances it, so adding more heroes than setHeroesCount
		// allowed throws IndexOutOfRangeException.
		userHeroes[curUnitIndex] = hero;
		curUnitIndex++;
	}

	public void sortHeores() {
		Array.Sort(userHeroes);
	}

	public Hero getUnit( int index ) {
		return userHeroes[index];
	}
}
