/*
 * Contract for objects advanced by the elapsed time since their last update.
 */
using System;

namespace CalviDex.ProjectedElements
{
    internal interface IAnimation
    {
        void Update(TimeSpan deltaTime);
    }
}
