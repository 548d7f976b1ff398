/// <summary>
/// The reward of a friend event (for example inviting friends): its type and amount, the booster
/// or artifact it names, and the hours of a timed reward.
/// </summary>
public class FriendEventConfig
{
	public RewardType eventRewardType;
	public int rewardAmount;
	public SpellKind spellKind;
	public ArtifactKind artifactKind;
	public int hours;
}
