/*
 * Wraps a finger-import form behind the clsIFImportUI interface: a caller sets connection values,
 * ID strings, image options and finger limits through the properties, then calls Display. Display
 * copies every stored value into a new frmFingerImport, runs that form's own Display, and can copy
 * the image bytes, image type and finger back from it. Values are read back through the same
 * properties afterwards. Apart from that copy-back, the properties only store and return their
 * fields.
 */
using MUGPDAIFImportUI;

namespace IxveRex
{
    /// <summary>
    /// Every member is an explicit interface implementation, so the properties and methods can only
    /// be reached through a clsIFImportUI reference, not through a clsIxveRex variable.
    /// </summary>
    public class clsIxveRex : clsIFImportUI
    {
        /// <summary>
        /// String fields start as empty strings, so Display passes "" to the form for any property
        /// the caller never set.
        /// </summary>
        private string m_sCommURL = "";
        private string m_sSQLServer = "";
        private string m_sDSN = "";
        private string m_sDBUserName = "";
        private string m_sDBPassword = "";
        private string m_sSite = "";
        private string m_sSI_ID = "";
        private string m_sUserName = "";
        private string m_sPassword = "";
        private string m_sTop_D_ID = "";
        private string m_sParent_D_ID = "";
        private string m_sD_ID = "";
        private string m_sTop_R_ID = "";
        private string m_sParent_R_ID = "";
        private string m_sR_ID = "";
        private string m_sF_ID = "";
        private string m_sFI_ID = "";

        /// <summary>
        /// Defaults to PNG, and can be replaced by the form's value after a successful Display when
        /// the return flag is on.
        /// </summary>
        private clsIFImportUI.MUGPDAImageType m_eImageType = clsIFImportUI.MUGPDAImageType.PNG;
        private string m_sFinger = "";

        /// <summary>
        /// Decides whether Display copies the image bytes, image type and finger back from the
        /// form.
        /// </summary>
        private bool m_bReturnImageByteArrayToCaller = false;
        /// <summary>
        /// Stays null until the caller sets ImageByteArray or a Display run returns true with the
        /// return flag on.
        /// </summary>
        private byte[] m_oImageByteArray = null;

        private bool m_bCompress = true;
        /// <summary>
        /// Has no initializer, so it is false until Local is set.
        /// </summary>
        private bool m_bLocal;

        private bool m_bLimitFingers = false;
        /// <summary>
        /// Null unless LimitedFingers is set; the count below is stored separately and is not taken
        /// from this array's length.
        /// </summary>
        private string[] m_sLimitedFingers = null;
        private int m_iNumLimitedFingers;

        string MUGPDAIFImportUI.clsIFImportUI.CommURL
        {
            get { return m_sCommURL; }
            set { m_sCommURL = value; }
        }
        bool MUGPDAIFImportUI.clsIFImportUI.Compress
        {
            get { return m_bCompress; }
            set { m_bCompress = value; }
        }
        string MUGPDAIFImportUI.clsIFImportUI.DBPassword
        {
            get { return m_sDBPassword; }
            set { m_sDBPassword = value; }
        }
        string MUGPDAIFImportUI.clsIFImportUI.DBUserName
        {
            get { return m_sDBUserName; }
            set { m_sDBUserName = value; }
        }
        string MUGPDAIFImportUI.clsIFImportUI.DSN
        {
            get { return m_sDSN; }
            set { m_sDSN = value; }
        }
        string MUGPDAIFImportUI.clsIFImportUI.D_ID
        {
            get { return m_sD_ID; }
            set { m_sD_ID = value; }
        }

        /// <summary>
        /// Runs one import session by moving this object's state into the form and, on request,
        /// pulling the result back.
        /// </summary>
        bool MUGPDAIFImportUI.clsIFImportUI.Display()
        {
            // A new form is built on each call, so nothing carries over between calls except what
            // these fields hold.
            frmFingerImport oFrmFIUI = new frmFingerImport();
            bool bReturn = false;

            oFrmFIUI.m_sCommURL = m_sCommURL;
            oFrmFIUI.m_sSQLServer = m_sSQLServer;
            oFrmFIUI.m_sDSN = m_sDSN;
            oFrmFIUI.m_sDBUserName = m_sDBUserName;
            oFrmFIUI.m_sDBPassword = m_sDBPassword;
            oFrmFIUI.m_sUserName = m_sUserName;
            oFrmFIUI.m_sPassword = m_sPassword;
            oFrmFIUI.m_sSite = m_sSite;
            oFrmFIUI.m_sSI_ID = m_sSI_ID;
            oFrmFIUI.m_sTop_D_ID = m_sTop_D_ID;
            oFrmFIUI.m_sParent_D_ID = m_sParent_D_ID;
            oFrmFIUI.m_sD_ID = m_sD_ID;
            oFrmFIUI.m_sTop_R_ID = m_sTop_R_ID;
            oFrmFIUI.m_sParent_R_ID = m_sParent_R_ID;
            oFrmFIUI.m_sR_ID = m_sR_ID;
            oFrmFIUI.m_sF_ID = m_sF_ID;
            oFrmFIUI.m_sFI_ID = m_sFI_ID;

            oFrmFIUI.m_bReturnImageByteArrayToCaller = m_bReturnImageByteArrayToCaller;
            oFrmFIUI.m_eImageType = m_eImageType;
            oFrmFIUI.m_bCompress = m_bCompress;
            oFrmFIUI.m_bLocal = m_bLocal;
            oFrmFIUI.m_sFinger = m_sFinger;
            oFrmFIUI.m_bLimitFingers = m_bLimitFingers;
            // Passes the array reference itself, so the form works with the same array the caller
            // set.
            oFrmFIUI.m_sLimitedFingers = m_sLimitedFingers;
            oFrmFIUI.m_iNumLimitedFingers = m_iNumLimitedFingers;

            // The form's own Display result becomes this method's return value.
            bReturn = oFrmFIUI.Display();

            // Both the flag and a true result are needed; with either one false, the image bytes,
            // image type and finger keep their earlier values. For example, a run that returns
            // false leaves the bytes from an earlier successful run in place.
            if (m_bReturnImageByteArrayToCaller)
            {
                if (bReturn)
                {
                    m_oImageByteArray = oFrmFIUI.m_oImageByteArray;
                    m_eImageType = oFrmFIUI.m_eImageType;
                    m_sFinger = oFrmFIUI.m_sFinger;
                }
            }

            return bReturn;
        }

        /// <summary>
        /// Has no cleanup work and returns 0.
        /// </summary>
        int MUGPDAIFImportUI.clsIFImportUI.DeInit()
        {
            return 0;
        }

        string MUGPDAIFImportUI.clsIFImportUI.FI_ID
        {
            get { return m_sFI_ID; }
            set { m_sFI_ID = value; }
        }
        string MUGPDAIFImportUI.clsIFImportUI.F_ID
        {
            get { return m_sF_ID; }
            set { m_sF_ID = value; }
        }
        string MUGPDAIFImportUI.clsIFImportUI.Finger
        {
            get { return m_sFinger; }
            set { m_sFinger = value; }
        }
        /// <summary>
        /// Returns whatever Display last copied back or the caller last set; it can be null.
        /// </summary>
        byte[] MUGPDAIFImportUI.clsIFImportUI.ImageByteArray
        {
            get { return m_oImageByteArray; }
            set { m_oImageByteArray = value; }
        }
        clsIFImportUI.MUGPDAImageType MUGPDAIFImportUI.clsIFImportUI.ImageType
        {
            get { return m_eImageType; }
            set { m_eImageType = value; }
        }
        bool MUGPDAIFImportUI.clsIFImportUI.Local
        {
            get { return m_bLocal; }
            set { m_bLocal = value; }
        }
        /// <summary>
        /// The getter returns false, and the setter drops the value it is given.
        /// </summary>
        bool MUGPDAIFImportUI.clsIFImportUI.KeepAlive
        {
            get { return false; }
            set {}
        }
        string MUGPDAIFImportUI.clsIFImportUI.Parent_D_ID
        {
            get { return m_sParent_D_ID; }
            set { m_sParent_D_ID = value; }
        }
        string MUGPDAIFImportUI.clsIFImportUI.Parent_R_ID
        {
            get { return m_sParent_R_ID; }
            set { m_sParent_R_ID = value; }
        }
        string MUGPDAIFImportUI.clsIFImportUI.Password
        {
            get { return m_sPassword; }
            set { m_sPassword = value; }
        }
        string MUGPDAIFImportUI.clsIFImportUI.R_ID
        {
            get { return m_sR_ID; }
            set { m_sR_ID = value; }
        }
        bool MUGPDAIFImportUI.clsIFImportUI.ReturnImageByteArrayToCaller
        {
            get { return m_bReturnImageByteArrayToCaller; }
            set { m_bReturnImageByteArrayToCaller = value; }
        }
        string MUGPDAIFImportUI.clsIFImportUI.SI_ID
        {
            get { return m_sSI_ID; }
            set { m_sSI_ID = value; }
        }
        string MUGPDAIFImportUI.clsIFImportUI.SQLServer
        {
            get { return m_sSQLServer; }
            set { m_sSQLServer = value; }
        }
        string MUGPDAIFImportUI.clsIFImportUI.Site
        {
            get { return m_sSite; }
            set { m_sSite = value; }
        }
        string MUGPDAIFImportUI.clsIFImportUI.Top_D_ID
        {
            get { return m_sTop_D_ID; }
            set { m_sTop_D_ID = value; }
        }
        string MUGPDAIFImportUI.clsIFImportUI.Top_R_ID
        {
            get { return m_sTop_R_ID; }
            set { m_sTop_R_ID = value; }
        }
        string MUGPDAIFImportUI.clsIFImportUI.UserName
        {
            get { return m_sUserName; }
            set { m_sUserName = value; }
        }
        bool MUGPDAIFImportUI.clsIFImportUI.LimitFingers
        {
            get { return m_bLimitFingers; }
            set { m_bLimitFingers = value; }
        }
        string[] MUGPDAIFImportUI.clsIFImportUI.LimitedFingers
        {
            get { return m_sLimitedFingers; }
            set { m_sLimitedFingers = value; }
        }
        /// <summary>
        /// Not checked against the length of LimitedFingers; both values go to the form unchanged.
        /// </summary>
        int MUGPDAIFImportUI.clsIFImportUI.NumLimitedFingers
        {
            get { return m_iNumLimitedFingers; }
            set { m_iNumLimitedFingers = value; }
        }
    }
}
