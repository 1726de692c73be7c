<?xml version="1.0" encoding="utf-8"?>
<!-- DocumentManagement.xml index definitions to the vault's index import (IndexManager, parameter dvName).
     Installed as {DMServer}/Settings/Default/IndexesTransform.xsl. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" indent="yes" />
  <xsl:param name="dvName" select="'DocuVault'" />
  <xsl:template match="/">
    <docuvault_settings docuvault_name="{$dvName}">
      <index_list>
        <xsl:for-each select="/DocumentManagementConfiguration/IndexDefinitions/Index">
          <index obj_name="{@IndexID}">
            <inx_type>
              <xsl:choose>
                <xsl:when test="DisplaySpecification/@Type = 'Number'">numeric</xsl:when>
                <xsl:otherwise>text</xsl:otherwise>
              </xsl:choose>
            </inx_type>
            <xsl:if test="DisplaySpecification/Length/@Value">
              <length><xsl:value-of select="DisplaySpecification/Length/@Value" /></length>
            </xsl:if>
            <description><xsl:value-of select="DisplaySpecification/Description/@Value" /></description>
          </index>
        </xsl:for-each>
      </index_list>
    </docuvault_settings>
  </xsl:template>
</xsl:stylesheet>
