/*
 * Three install-menu buttons each pass a fixed code to the callback given to SetData: Start passes
 * 1, transfer code passes 2 and reinstall passes 3.
 */
using UnityEngine;
using System;

public class PainInstallMenuWindow : WindowBaseUI {

	Func<int, bool> m_ClickFunc = null;

	public override void Awake()
	{
		base.Awake();
		Create();
    }
	
	public void Create()
	{
    }

	public void SetData( bool userNewEnable, Func<int, bool> func )
	{
		m_ClickFunc = func;
	}
	
	public void OnClickStart()
	{
		// If no callback has been set, any of the buttons just closes the window.
		if( m_ClickFunc != null )
		{
			m_ClickFunc( 1 );
		}
		else
		{
			Close( false );
		}
	}
	
	public void OnClickTransferCode()
	{
		if( m_ClickFunc != null )
		{
			m_ClickFunc( 2 );
		}
		else
		{
			Close( false );
		}
	}
	
	public void OnClickReInstall()
	{
		if( m_ClickFunc != null )
		{
			m_ClickFunc( 3 );
		}
		else
		{
			Close( false );
		}
	}
}
