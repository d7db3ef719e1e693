/*
 * Contract for a test or test group placed on a GameObject, comparable so that tests can be
 * ordered. It exposes an enable switch, group lookup, expected-exception and assertion success
 * rules, a timeout, an ignore flag and platform exclusion.
 */
using System;
using UnityEngine;

namespace UnityTest
{
    public interface ITestComponent : IComparable<ITestComponent>
    {
        void EnableTest(bool enable);
        bool IsTestGroup();
        GameObject gameObject { get; }
        string Name { get; }
        ITestComponent GetTestGroup();
        bool IsExceptionExpected(string exceptionType);
        bool ShouldSucceedOnException();
        double GetTimeout();
        bool IsIgnored();
        bool ShouldSucceedOnAssertions();
        bool IsExludedOnThisPlatform();
    }
}
