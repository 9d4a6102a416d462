using Xunit;

namespace GameTests;

// The engine stand-in and the game keep static state: tests run one at a time.
[CollectionDefinition("game", DisableParallelization = true)]
public class GameCollection { }
