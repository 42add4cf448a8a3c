/*
 * Loads an asset through ResourcesUtil; only with mainFramework false is the path cut at its first
 * dot, so "ui/icon.png" becomes "ui/icon".
 */
using UnityEngine;

namespace MathTest
{
    /// <summary>
    /// 负责加载资源
    /// </summary>
    public class MathGameResources
    {
        public static T Load<T>(string path, bool mainFramework = true) where T : UnityEngine.Object
        {
            string _path = path.Split(new char[] { '.' })[0];

            if (mainFramework)
            {
                _path = path;
            }

            return ResourcesUtil.Load<T>(_path);
        }
    } 
}
