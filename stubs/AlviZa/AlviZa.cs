// Stand-in for the AlviZa namespace: GameController only names it in a using.
namespace AlviZa { }
