/// <summary>
/// Pairs an item template with the slot it is worn in. It can be built from a template, from a
/// template and slot, or from saved JSON, and it writes JSON back. Only wrist slots are saved
/// explicitly; other slots come back from the template.
/// </summary>
public class EquipmentItem
{
	private ItemTemplate m_template;
	private Slot m_currentSlot;
	
	public EquipmentItem(ItemTemplate template, Slot slot){
		m_template = template;
		m_currentSlot = slot;
	}
	
	public EquipmentItem(ItemTemplate template){
		m_template = template;
		m_currentSlot = m_template.ItemSlot;
	}
	
	public EquipmentItem( JSON jSON)
	{
		int id= jSON.ToInt("id");
		m_template = ItemTemplateManager.getTemplate( id);
		// An explicit slot wins. Otherwise a generic Wrist item loads onto the right wrist.
		if(jSON.ContainsJSON("sl"))
		{
			m_currentSlot = (Slot)jSON.ToInt("sl");
		}
		else if (m_template != null)
		{
			m_currentSlot = m_template.ItemSlot;
			if(m_currentSlot == Slot.Wrist){
				m_currentSlot = Slot.RightWrist;
			}
		}
	}
	
	public ItemTemplate Template{
		get{return m_template;}
		set{m_template = value;}
	}
	
	public Slot CurrentSlot{
		get{return m_currentSlot;}
		set{m_currentSlot = value;}
	}

	

	internal EquipmentItem Copy()
	{
		return new EquipmentItem(m_template, m_currentSlot);
	}
	
	internal JSON ToJSON(){
		JSON jSON = new JSON();
		jSON["id"] = m_template.ItemID;
		// Only left and right wrist items store "sl", which the JSON constructor reads back.
		if(m_currentSlot == Slot.LeftWrist|| m_currentSlot == Slot.RightWrist)
		{
			jSON["sl"] = (int)m_currentSlot;
		} 
		return jSON;
	}
}
