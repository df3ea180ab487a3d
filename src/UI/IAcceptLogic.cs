/*
 * Lets a type receive a logic object of type T.
 */
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine;

namespace UI
{
    public interface IAcceptLogic<T>
    {
        void AcceptLogic(T logic);
    }
}
