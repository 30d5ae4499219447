/// <summary>
/// Listener signatures for Messenger: no argument, one or two.
/// </summary>
public delegate void Callback();
public delegate void Callback<T>(T arg1);
public delegate void Callback<T, U>(T arg1, U arg2);
