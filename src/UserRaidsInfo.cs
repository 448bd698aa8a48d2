/// <summary>
/// Pairs a raid id with a timestamp. Each setter mutates the struct and returns a copy, so keep the
/// final result of a chain.
/// </summary>
public struct UserRaidsInfo {
	private int raidID;

	private int timestamp;

	public UserRaidsInfo setRaidID( int id ) {
		raidID = id;
		return this;
	}

	public UserRaidsInfo setTimestamp( int timestamp ) {
		this.timestamp = timestamp;
		return this;
	}

	public int RaidID {
		get { return raidID; }
	}

	public int Timestamp {
		get { return timestamp; }
	}
}
