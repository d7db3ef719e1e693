/*
 * Write-only settings for an AssertionComponent's frame-based and time-based checks: when each
 * check starts, how often it repeats and whether it repeats. The configured component can be read
 * back.
 */
using UnityEngine;

namespace UnityTest
{
    public interface IAssertionComponentConfigurator
    {
        int UpdateCheckStartOnFrame { set; }
        int UpdateCheckRepeatFrequency { set; }
        bool UpdateCheckRepeat { set; }
        float TimeCheckStartAfter { set; }
        float TimeCheckRepeatFrequency { set; }
        bool TimeCheckRepeat { set; }
        AssertionComponent Component { get; }
    }
}
