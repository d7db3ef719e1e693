/// <summary>
/// Shared enums and interfaces: whether a container holds a whole hero or a fragment, hero sort
/// keys, message box layouts, nine screen anchors, a UI manager lifecycle and a test result shape.
/// </summary>
public enum ContainerType {
    HERO_WHOLE = 0,
    HERO_FRAGMENT = 1,
}

public enum HeroSortType {
    LEVEL = 0,
    STARLEVEL = 1,
    TYPE = 2,
    TIME = 3,
    POWER = 4,
    HP = 5,
    COUNTRY = 6,
    RANK = 7,
    TOTALTYPE = 8,
    DEX_ID = 9,
    SELL_PRICE = 10,
    HERO_TYPE = 11,
}

public enum MessageBoxType {
    SINGLE_CONFIRM = 0,
    CONFIRM_CANCLE = 1,
    MB_OK = SINGLE_CONFIRM,
    MB_YESNO = CONFIRM_CANCLE,
}

/// <summary>
/// Values run row by row, left to right, so value / 3 gives the row and value % 3 the column; Right
/// is 5, row 1 column 2.
/// </summary>
public enum ScreenPosition {
    UpperLeft = 0,
    UpperMiddle = 1,
    UpperRight = 2,
    Left = 3,
    Middle = 4,
    Right = 5,
    LowerLeft = 6,
    LowerMiddle = 7,
    LowerRight = 8,
}

public interface IUIManager {
    void close(object arg);
    void open(object arg);
    void reopen(object arg);
    void destory(object arg);
    void hide(object arg);
}

public interface ITestResult {
    UnityTest.TestResultState ResultState { get; }
    string Message { get; }
    bool Executed { get; }
    string Name { get; }
    string FullName { get; }
    string Id { get; }
    bool IsSuccess { get; }
    double Duration { get; }
    string StackTrace { get; }
}
