/*
 * Lets an object expose a read-only ParameterTexture together with a settable integer
 * parameterIndex.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

namespace Coffee.UIExtensions
{
    public interface IParameterTexture
    {
        int parameterIndex { get; set; }

        ParameterTexture ptex { get; }
    }
}
