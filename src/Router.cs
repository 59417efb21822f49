using UnityEngine.SceneManagement;

public class Router
{
	protected static Router instance = null;

	public void nagivate(string scene)
	{
		SceneManager.LoadScene(scene);
	}

	public static Router get_instance()
	{
		if (instance == null)
		{
			instance = new Router();
		}
		return instance;
	}
}
