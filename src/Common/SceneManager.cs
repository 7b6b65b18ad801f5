using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// Scene names under which arguments for a scene's controller are kept.
    /// </summary>
    public enum SceneNames
    {
    }

    /// <summary>
    /// Keeps the arguments handed to each scene; a scene's controller fetches its own with GetArgs.
    /// </summary>
    public class SceneManager : SingletonMonoBehaviour<SceneManager>
    {
        /// <summary>Marks a class as the arguments of a scene.</summary>
        public interface ISceneArgs
        {
        }

        private readonly Dictionary<SceneNames, ISceneArgs> _args = new Dictionary<SceneNames, ISceneArgs>();

        /// <summary>The arguments kept for sceneName, or null when there are none of type T.</summary>
        public T GetArgs<T>(SceneNames sceneName) where T : class, ISceneArgs, new()
        {
            _args.TryGetValue(sceneName, out var args);
            return args as T;
        }
    }
}
