using System;

/// <summary>
/// Класс атрибут с именем префаба.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class PrefabName : Attribute
{
	public readonly string prefabName;

	/// <summary>
	/// Конструктор с именем префаба
	/// </summary>
	/// <param name="prefabName">Имя префаба</param>
	public PrefabName(string prefabName)
	{
		this.prefabName = prefabName;
	}
}
