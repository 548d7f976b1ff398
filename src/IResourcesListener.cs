/// <summary>
/// A view of one resource (lives, rubies, mail ...) that GuiBase refreshes when that resource
/// changes. Listeners register themselves through GuiBase.AddResourceListener.
/// </summary>
public interface IResourcesListener
{
	void UpdateResources();
	void AnimateListener();
	ResourceType GetResourceType();
}
