// the design scenes, by name; the value is the train's index in MgrData.m_TrainUnlock
public enum Type_DesignScene {
	D_Car = 0,
	D_Circus = 1,
	D_Farm = 2,
	D_Mineral = 3,
	D_Passenger = 4,
	D_Zoo = 5,
}
