<?xml version="1.0" encoding="utf-8"?>
<!-- DocumentManagement.xml document types to the vault's retrieval formats, one format per active
     document type listing its indexes in use (FormatManager, parameter dvName).
     Installed as {DMServer}/Settings/Default/FormatTransform.xsl. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" indent="yes" />
  <xsl:param name="dvName" select="'DocuVault'" />
  <xsl:template match="/">
    <docuvault_settings docuvault_name="{$dvName}">
      <format_list>
        <xsl:for-each select="/DocumentManagementConfiguration/DocumentTypes/Document[@Active = 'true']">
          <format obj_name="{@DocumentID}">
            <description><xsl:value-of select="@Description" /></description>
            <xsl:for-each select="Index[@InUse = 'true']">
              <field obj_name="{@IndexID}" />
            </xsl:for-each>
          </format>
        </xsl:for-each>
      </format_list>
    </docuvault_settings>
  </xsl:template>
</xsl:stylesheet>
