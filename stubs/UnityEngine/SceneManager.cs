// Unity 엔진 대역(stand-in): 실제 Unity가 아니다. 씬 파일 대신 플레이어에 이름으로 등록된 빌더가 씬을 만든다.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static string pendingScene;

        // 프레임 끝에 DontDestroyOnLoad가 아닌 오브젝트를 모두 지우고 그 씬을 만든다
        public static void LoadScene(string sceneName)
        {
            pendingScene = sceneName;
        }
    }
}
