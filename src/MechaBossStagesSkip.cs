/// <summary>
/// The boss's stage skip (editor shortcut Ctrl+B).
/// </summary>
public partial class MechaBossStages {
	/// <summary>
	/// Ends the current stage as if its target had died: the shroud, then the arms, then the core.
	/// </summary>
	public void NextStage() {
		switch (currentStage) {
		case MechaBossStage.Shroud:
			OnShroudKilled(mechaShroud);
			break;
		case MechaBossStage.Arms:
			OnArmsKilled();
			break;
		case MechaBossStage.Jumpjet:
			OnBossKilled(mechaCore);
			break;
		}
	}
}
