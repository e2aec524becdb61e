// Stand-in for Unity's engine assembly attributes: lets the game, the example host and the tests reach the engine's internal hooks.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Game")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Example")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
