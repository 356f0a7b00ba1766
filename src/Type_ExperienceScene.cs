// the experience scenes, by name; the value is the experience's index in MgrData.m_ExpUnlock
public enum Type_ExperienceScene {
	E_Forest = 0,
	E_Harbour = 1,
	E_Airport = 2,
	E_Snow = 3,
	E_Bridge = 4,
	E_City = 5,
}
