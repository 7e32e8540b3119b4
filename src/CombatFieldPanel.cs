/*
Скроллирующееся по горизонтали боевое поле, которое содержит карты юзера и босса.
Задача - табанить и скроллить карты
*/

using System.Collections;
using Tyrant.Utils;
using UnityEngine;

public class CombatFieldPanel : MonoBehaviour 
{
	protected const float FIELD_WIDTH = 860;
	protected const float CARD_MARGIN = 80;//отступ под карту для табанья
	protected const float LEFT_MARGIN = 240;//отступ под плашку босса
	
	public Transform BackgroundAnchor1;
	public Transform BackgroundAnchor2;
	
	//Табанье
	private bool _toggle = false;
	
	//скроллинг
	private float _edge = 0.0f;//левый край самой левой карты НЕ длинной карты
	private float Edge
	{
		get 
		{
			// Zero means not yet measured, so panning right falls back to one screen width to the
			// left.
			return _edge == 0.0f ? -Screen.width : _edge;
		}
	}
	
	//Табанье
	public void PanLeft()
	{
		PanTo( 0.0f );
	}
	public void PanRight()
	{
		PanTo( Edge );
	}	
	public void TogglePan()
	{
		if (_toggle)
			PanLeft();
		else
			PanRight();
		
		_toggle = !_toggle;
	}
	
	public void PanTo( CombatCard card )
	{
		if( card == null || !card.IsActive )
			return;
		
		float px = card.transform.position.x;
		
		// Card sits within CARD_MARGIN of the right edge: the field moves left from where it is by
		// the shortfall. Example: px 820 with the field at 0 gives 0 + 860 - 820 - 80 = -40.
		if( px + CARD_MARGIN > FIELD_WIDTH )
		{//справа меньше пары пикселей, не доскроллили до конца					
			px = transform.localPosition.x + FIELD_WIDTH - px - CARD_MARGIN;
		}
		else if( px < LEFT_MARGIN )
		{//левая карта улетела за босса
			px = 0;
		}
		else
		{
			// Card already fully visible; no pan.
			return;
		}
		
		PanTo( px );
	}
	
	public void PanTo( float x )
	{
		AnimateTo( ScreenUtil.ToWholeVector( new Vector3( x, transform.position.y, transform.position.z ) ) );
	}
	
	private void AnimateTo( Vector3 dest )
	{
		Hashtable args = new Hashtable();
		args.Add( "isLocal", true );
		args.Add( "position", dest );						
		args.Add( "time", 0.5 );
		iTween.MoveTo( gameObject, args );
	}
	
	//скроллинг
	/// <summary>
	/// сбросить левый край (левость он мерит в лоу, в хай скейлы будет пизда хз), пересчитается при следующем доборе карт
	/// </summary>
	public void ResetEdge()
	{
		_edge = 0.0f;
	}
	
	/// <summary>
	/// попытаться обновить левый край
	/// </summary>
	/// <param name='card'>
	/// Карта
	/// </param>
	public void TrySetEdge( CombatCard card )
	{
		if(card == null || !card.IsActive)
			return;
			
		float left = card.transform.localPosition.x;
		// Adds the parent offset so edges of cards in different rows compare in one space.
		left += card.transform.parent.localPosition.x;//ищем в мировых а не локальных координатах
		
		// _edge only ever decreases, keeping the leftmost-reaching card until ResetEdge.
		if(-left < _edge)//мало ли :)
			_edge = -left;
	}
	
	/// <summary>
	/// попытаться проскроллить поле
	/// </summary>
	/// <param name='x'>
	/// dX, такая хуйня
	/// </param>
	public void TryScrollBy( float x )
	{
		// Skips scrolling when the cards fit within FIELD_WIDTH or the edge is still unmeasured
		// (0).
		if( _edge > -FIELD_WIDTH )//все либо без выезда за экран, либо не посчитано
			return;
		
		Vector3 origin = transform.localPosition;
		float newx = origin.x + x;
		
		if (newx > 0)
			newx = 0;
		else if(newx < (_edge - LEFT_MARGIN + FIELD_WIDTH))//справа не вышли за экран
			newx = _edge - LEFT_MARGIN + FIELD_WIDTH;
		
		transform.localPosition = new Vector3(newx, origin.y,origin.z);
	}
}
