// Stand-in for UnityEngine.UI.Text: holds its string and font settings; line layout is estimated by TextGenerator.
namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		readonly TextGenerator m_Generator = new TextGenerator();
		string m_Text = "";
		public string text { get => m_Text; set => m_Text = value ?? ""; }
		public int fontSize { get; set; } = 14;
		public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;
		public TextGenerationSettings GetGenerationSettings(Vector2 extents) =>
			new TextGenerationSettings { fontSize = fontSize, generationExtents = extents };
		public TextGenerator cachedTextGenerator
		{
			get { m_Generator.Populate(text, GetGenerationSettings(rectTransform ? rectTransform.rect.size : Vector2.zero)); return m_Generator; }
		}
	}
}
