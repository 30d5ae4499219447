public static class Part002 { public static int Run() => 1; }
