/*
 * Stand-in for Unity Test Tools (asset-store plugin): the test component, test result and assertion
 * component types that the project's UnityTest interfaces name. Nothing in the game runs them.
 */
namespace UnityTest
{
    public class TestComponent { }

    public class TestResult { }

    public class AssertionComponent { }
}
