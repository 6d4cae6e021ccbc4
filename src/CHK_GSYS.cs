/*
 * Stores the chosen text language as one byte in a file named language under
 * Application.persistentDataPath, then applies it through TEXT and attaches GSYS to the MainCamera
 * object. getLanguage returns 99 when the file can't be opened or read, and Start turns that into
 * 0 for a Japanese system language and 1 otherwise, then writes it and reads it back.
 */
using UnityEngine;
using GTEXT;

public class CHK_GSYS : MonoBehaviour
{
    public static void setLanguage( int mode , int deb_out = 0 )
    {
        System.IO.FileStream fileStream	= null;
        byte[] readBytes				= new byte[1];

        // A nonzero deb_out leaves a stored 2 in place.
        if (deb_out != 0)
        {
            if (getLanguage() == 2)
            {
                return;
            }
        }

        readBytes[0] = (byte)mode;

		try{
            // OpenOrCreate doesn't truncate the file, so only the first byte changes; any error is
            // swallowed.
            fileStream = new System.IO.FileStream( Application.persistentDataPath + "/language", System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write );
            fileStream.Write( readBytes, 0, 1 );
        }catch( System.Exception ){
        }finally{
            try{
                if( fileStream != null ){
                    fileStream.Close();
                    fileStream.Dispose();
                }
            }catch( System.Exception ){
            }
        }
    }

    public static int getLanguage()
    {
        System.IO.FileStream fileStream	= null;
        byte[] readBytes				= new byte[1];

		try{
            fileStream = new System.IO.FileStream( Application.persistentDataPath + "/language", System.IO.FileMode.Open, System.IO.FileAccess.Read );
            fileStream.Read( readBytes, 0, 1 );
        }catch( System.Exception ){
			// An existing empty file returns 0, since Read copies nothing into the zeroed buffer.
			readBytes[ 0 ] = 99;
        }finally{
            try{
                if( fileStream != null ){
                    fileStream.Close();
                    fileStream.Dispose();
                }
            }catch( System.Exception ){
            }
        }


        return readBytes[0];
    }



    void Awake()
    {
        Camera cam = this.GetComponent<Camera>();
        cam.backgroundColor = Color.Lerp( Color.black, Color.black, 0.0f );
    }


    // Use this for initialization
    void Start ()
    {
		int mode = getLanguage();
		if( mode == 99 ) {
            if (Application.systemLanguage == SystemLanguage.Japanese)
            {
                setLanguage(0, 0);
            }
            else
            {
                setLanguage(1, 0);
            }
            mode = getLanguage();
		}

        switch ( mode ) {
        	case	0:
				TEXT.SetLanguageJp();
        		break;
        	case	1:
				TEXT.SetLanguageEn();
        		break;
        	// Any other value, such as 2 or a 99 left by a failed write, is rewritten as 0 and
        	// shown in Japanese.
        	default:
				setLanguage( 0, 0);
				TEXT.SetLanguageJp();
        		break;
        }

        GameObject    obj  = GameObject.Find("MainCamera");
        obj.AddComponent<GSYS>();
        this.enabled = false;
    }
}
