/*
 * On Start, loads each listed scene in array order, using LoadSceneAsync or LoadScene and one
 * shared LoadSceneMode that defaults to Additive.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScenesLoadingManage : MonoBehaviour
{
    [SerializeField]
    private string[] scenesNames;
    [SerializeField]
    private bool isAsync;
    [SerializeField]
    private LoadSceneMode loadSceneMode = LoadSceneMode.Additive;

	void Start ()
    {
        if (isAsync)
        {
            foreach (string sceneName in scenesNames)
            {
                // The async operations are not awaited, so Start returns before these scenes have
                // loaded.
                SceneManager.LoadSceneAsync(sceneName, loadSceneMode);
            }
        }
        else
        {
            foreach (string sceneName in scenesNames)
            {
                SceneManager.LoadScene(sceneName, loadSceneMode);
            }
        }
    }
}
