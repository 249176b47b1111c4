/// <summary>
/// The tester's switches of a debug spin service: each one biases a feature (or forces the
/// result grid) on every later spin until turned off.
/// </summary>
public interface IDebugSpinService {
	void setScatterDebug(bool isEnabled);
	void setBonusDebug(bool isEnabled);
	void setWildDebug(bool isEnabled);
	void setJackpotDebug(bool isEnabled);
	void setMysteryBoxDebug(bool isEnabled);
	void setSackDebug(bool isEnabled);
	void setDragonDebug(bool isEnabled);
	void setSideBarDebug(bool isEnabled);
	void setPuzzleDebug(bool isEnabled);
	void setCoinRainDebug(bool isEnabled);
	void setGenieDebug(bool isEnabled);
	void setMatchAnyGenieDebug(bool isEnabled);
	void setMatchAnyWildDebug(bool isEnabled);
	void setRespinDebug(bool isEnabled);
	void setLuckyCallDebug(bool isEnabled);
	void setSymbolOddsScatterChangeDebug(bool isEnabled);
	void setChallengeDebug(bool isEnabled);
	void setResultSet(bool isEnabled);
	void updateResultSet(DebugMenu.ResultSetButton[][] resultSetButtons);
}
