/// <summary>
/// Serializable enumeration of store targets, each member pinned to an explicit integer value.
/// </summary>
[System.Serializable]
public enum AppStore {
	bakno = 0,
	MacAppStore = 1,
	iOSAppStore = 2,
	Google = 3,
	Amazon = 4,
	Samsung = 5,
	TresDm = 6
}
